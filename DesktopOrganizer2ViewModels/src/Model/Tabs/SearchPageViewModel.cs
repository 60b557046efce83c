/*
 * Holds the search page's text: a localized typing prompt read once at construction, and the Query
 * string, which starts empty and notifies its binding on every assignment.
 */
using System;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.DataModels.UI.Tiles;
using DesktopOrganizer2.Enum;
using System.Windows;
using MahApps.Metro.IconPacks;
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.ViewModels.Metadata;
using DesktopOrganizer2.I18N;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.DDD;

namespace DesktopOrganizer2.ViewModels.Model.Tabs
{
    public class SearchPageViewModel : DesktopOrganizerViewModelBase
    {
        public SearchPageViewModel()
        {
            _query = String.Empty;
            this.StartTypingToSearch = TextProvider.StartTypingToSearch;
        }

        public string StartTypingToSearch { get; private set; }

        private string _query;

        public string Query
        {
            get { return _query; }
            // The change is raised even when the new query equals the old one, because no
            // comparison is made.
            set
            {
                _query = value;
                RaisePropertyChanged("Query");
            }
        }
    }
}

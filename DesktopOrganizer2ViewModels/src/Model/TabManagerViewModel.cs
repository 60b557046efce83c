/*
 * Manages the tabs of one tab strip. It stamps each added tab with this manager's identifier and
 * with header text and icon taken from TabMetadata. It also tracks which tab is focused and
 * whether the tab buttons show. Every change is announced by raising the property name by hand.
 */
using System;
using System.Collections.ObjectModel;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using DesktopOrganizer2.ViewModels.Metadata;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class TabManagerViewModel : DesktopOrganizerViewModelBase
    {
        private Guid _identifier;
        private ObservableCollection<ITab> _tabs;

        public TabManagerViewModel()
        {
            _tabs = new ObservableCollection<ITab>();
            // A new id for each manager; added tabs store it in TabManagerId, so each tab records
            // its owner.
            _identifier = System.Guid.NewGuid();

            if (ViewModelBase.IsInDesignModeStatic)
            {
                // Buttons are visible in the designer and hidden at run time until
                // SetTabButtonVisible is called.
                TabButtonsAreVisible = true;
                return;
            }
            TabButtonsAreVisible = false;
            
        }

        public Guid Identifier => _identifier;

        public void SetTabButtonVisible(bool visible)
        {
            TabButtonsAreVisible = visible;
            RaisePropertyChanged("TabButtonsAreVisible");
        }

        public bool TabButtonsAreVisible { get; private set; }

        /// <summary>
        /// Clears Focused on every tab and sets it only on tabs whose Id matches. If none matches,
        /// all tabs end unfocused and SelectedTab keeps its previous value. If several tabs share
        /// the id, the last one becomes SelectedTab.
        /// </summary>
        public void FocusTab(Guid id)
        {
            foreach (ITab tabInCollection in _tabs)
            {
                tabInCollection.Focused = false;
                if (tabInCollection.Id == id)
                {
                    tabInCollection.Focused = true;
                    SelectedTab = tabInCollection;
                    RaisePropertyChanged("SelectedTab");
                }
            }
        }


        public ITab SelectedTab { get; private set; }


        public void AddTab(ITab item)
        {
            item.TabManagerId = _identifier;
            
            // Metadata is looked up by the tab's runtime type: Item2 supplies the icon and Item1
            // the header text.
            item.Icon = TabMetadata.GetMetaDataForTab(TextProvider)[item.GetType()].Item2;
            item.HeaderText = TabMetadata.GetMetaDataForTab(TextProvider)[item.GetType()].Item1;
            _tabs.Add(item);
            RaisePropertyChanged("Tabs");
        }


        public void RemoveTab(ITab tab)
        {
            // Removing a tab leaves SelectedTab and the focus flags unchanged.
            _tabs.Remove(tab);
            RaisePropertyChanged("Tabs");
        }
        public ObservableCollection<ITab> Tabs
        {
            get { return _tabs; }
            // Replacing the collection raises Tabs so bindings switch to the new instance.
            set
            {
                _tabs = value;
                RaisePropertyChanged("Tabs");
            }
        }
    }
}

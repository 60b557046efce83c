/*
 * Application list tab that places the menu toggle on its grid once loaded. It implements IHasId
 * explicitly by forwarding Id to TabBase's Id, so both hold one value.
 */
using System;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Interfaces;
using MahApps.Metro.IconPacks;
using System.Windows;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for ListApplicationsView.xaml
    /// </summary>
    public partial class ListApplicationsView : TabBase, IHasId
    {
        public ListApplicationsView()
        {
            InitializeComponent();

            Loaded += ListApplicationsView_Loaded;

           
        }

        void ListApplicationsView_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceMenuToggleOn(grid);
        }

        Guid IHasId.Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                base.Id = value;
            }
        }
    }
}

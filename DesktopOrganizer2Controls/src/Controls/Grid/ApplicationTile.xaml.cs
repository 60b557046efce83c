/*
 * A tile for one application. A click on the tile starts its FullPath, the delete icon raises a
 * DeleteApplicationTileEvent with the tile's Id through Domain, and the elevated-start icon starts
 * FullPath with true as a second argument. Each handler reads a
 * DataModels.UI.Tiles.ApplicationTile from the data context and does nothing without one. Because
 * MouseLeftButtonDown bubbles, each handler skips events already marked handled and marks its own
 * as handled. This way a click that has already triggered one action does not trigger a second one
 * in an enclosing element.
 */
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.UI.Tiles;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.DDD;

namespace DesktopOrganizer2.Controls.Grid
{
    /// <summary>
    /// Interaction logic for ApplicationTile.xaml
    /// </summary>
    public partial class ApplicationTile : ControlBase
    {
       
        public ApplicationTile()
        {
            this.InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            DataModels.UI.Tiles.ApplicationTile applicationTile = this.DataContext as DataModels.UI.Tiles.ApplicationTile;
            if (applicationTile != null)
            {
                IProcessStarter processStarter = Ioc.resolver.GetInstance<IProcessStarter>();
                processStarter.Start(applicationTile.FullPath);
            }
            // The event is marked handled even without an application tile, so the click stops
            // here either way.
            e.Handled = true;
        }

        private void DeleteIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            DataModels.UI.Tiles.ApplicationTile applicationTile = this.DataContext as DataModels.UI.Tiles.ApplicationTile;
            if (applicationTile != null)
            {
                // Deletion is not done here. The event carries only the Id, and whatever handles
                // DeleteApplicationTileEvent in Domain must remove the tile.
                DDD.Domain.Raise(new DeleteApplicationTileEvent(){
                Id = applicationTile.Id
                });
            }
            e.Handled = true;
        }

        private void ElevatedStartIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            DataModels.UI.Tiles.ApplicationTile applicationTile = this.DataContext as DataModels.UI.Tiles.ApplicationTile;
            if (applicationTile != null)
            {
                IProcessStarter processStarter = Ioc.resolver.GetInstance<IProcessStarter>();
                // Passing true is the only difference from the plain tile click.
                processStarter.Start(applicationTile.FullPath, true);
            }
            e.Handled = true;
        }
    }
}
